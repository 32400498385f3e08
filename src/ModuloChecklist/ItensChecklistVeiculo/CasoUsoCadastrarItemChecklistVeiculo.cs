/*
 * Registers a new vehicle checklist item through two commands. One lets the repository generate
 * the identity, and the other takes the identity from the caller and refuses it when it is already
 * in use. Both turn the raw checklist id and name into value objects and run the same
 * pre-validation. They then share one private Handle that builds the aggregate, adds it inside a
 * unit of work and returns a registered event. Failures come back as a single event, never as
 * exceptions.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

using Solribex.Dominio.Modelo;
using Solribex.Dominio.Aplicacao;
using Solribex.Domain.Application;

using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;

using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoItemChecklistVeiculo;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistVeiculo;

using Solribex.Domain.Application.Messaging;

using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistVeiculo;

using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistVeiculo.Eventos;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloChecklist.ItensChecklistVeiculo
{
    internal sealed class CasoUsoCadastrarItemChecklistVeiculo
        : CommandHandler<CadastrarItemChecklistVeiculo>,
          CommandHandler<CadastrarItemChecklistVeiculoComIdentidade>
    {
        private readonly RepositorioItemChecklistVeiculo repositorioItemChecklistVeiculo;
        private readonly RepositorioChecklistVeiculo repositorioChecklistVeiculo;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarItemChecklistVeiculo(RepositorioItemChecklistVeiculo repositorioItemChecklistVeiculo,
                                        RepositorioChecklistVeiculo repositorioChecklistVeiculo,
                                        UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioItemChecklistVeiculo = repositorioItemChecklistVeiculo;
            this.repositorioChecklistVeiculo = repositorioChecklistVeiculo;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarItemChecklistVeiculo request, CancellationToken cancellationToken)
        {
            // Building the value objects first means whatever their constructors enforce runs
            // before any repository call.
            var atributos = new Atributos(request.ChecklistVeiculo, request.Nome);

            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            // A non-null result is the failure event and is returned as is; null means validation
            // passed.
            if (erros != null) return erros;

            // A new identity is requested only after validation passes, so rejected commands never
            // ask the repository for one.
            var identidade = await repositorioItemChecklistVeiculo.CriarNovaIdentidade(cancellationToken).NoSync();

            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarItemChecklistVeiculoComIdentidade request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.ChecklistVeiculo, request.Nome);

            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null) return erros;

            var identidade = new IdentidadeItemChecklistVeiculo(request.Identidade);

            // This check runs after pre-validation. A command with both a taken name and a taken
            // identity therefore reports only the name.
            var identidadeEncontrada = await repositorioItemChecklistVeiculo.Existe(identidade, cancellationToken).NoSync();

            if (identidadeEncontrada)
                return Resultado.Evento(new IdentidadeItemChecklistVeiculoJaExiste(request.Identidade));

            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }

        /// <summary>
        /// Returns null on success or a one-event result on failure. The name is checked first, so
        /// when the name is taken and the checklist is also missing, only the name event is
        /// returned.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado = await repositorioItemChecklistVeiculo.NomeExiste(atributos.Nome, cancellationToken).NoSync();

            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeItemChecklistVeiculoJaExiste(atributos.Nome.Valor));

            var checklistVeiculoFoiEncontrado =
                await repositorioChecklistVeiculo.Existe(atributos.ChecklistVeiculo, cancellationToken).NoSync();

            if (!checklistVeiculoFoiEncontrado)
                return Resultado.Evento(new ChecklistVeiculoNaoEncontrado(atributos.ChecklistVeiculo.Valor));

            return null;
        }

        /// <summary>
        /// This is the common path for both commands once the identity is known: it creates the
        /// aggregate, adds it in a unit of work and reports it. Adicionar runs before Commit, and
        /// Commit is skipped if anything before it throws.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeItemChecklistVeiculo identidade, Atributos atributos, CancellationToken cancellationToken)
        {
            var itemChecklistVeiculo = new ItemChecklistVeiculo(identidade, atributos.ChecklistVeiculo, atributos.Nome);

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioItemChecklistVeiculo.Adicionar(itemChecklistVeiculo, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event values are read back from the new aggregate rather than from the request.
            return Resultado.Evento(
                new ItemChecklistVeiculoCadastrado(itemChecklistVeiculo.Identidade.Valor,
                                              itemChecklistVeiculo.IdentidadeChecklistVeiculo.Valor,
                                              itemChecklistVeiculo.Nome.Valor));
        }

        /// <summary>
        /// Holds the command's checklist id and name as value objects, so both Handle methods can
        /// pass them to validation and creation without rebuilding them.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly IdentidadeChecklistVeiculo ChecklistVeiculo;

            public readonly NomeEntidade Nome;

            public Atributos(int checklistVeiculo, string nome)
            {
                ChecklistVeiculo = new IdentidadeChecklistVeiculo(checklistVeiculo);
                Nome = new NomeEntidade(nome);
            }
        }
    }
}
