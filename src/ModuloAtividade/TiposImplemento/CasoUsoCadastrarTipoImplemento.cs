/*
 * Registers a new TipoImplemento from either of two commands: in one the repository issues the
 * identity, in the other the caller supplies it. Both first turn the request into Atributos and
 * run PreValidacao, which checks that the name is unique and, when a checklist is given, that the
 * checklist exists. The identity-supplying path also rejects an identity already in use. Both then
 * share the private Handle overload, which builds the aggregate, adds it inside a unit of work and
 * returns the registration event.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoImplemento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistImplemento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.TiposImplemento
{
    internal sealed class CasoUsoCadastrarTipoImplemento : CommandHandler<CadastrarTipoImplemento>, CommandHandler<CadastrarTipoImplementoComIdentidade>
    {
        private readonly RepositorioTipoImplemento repositorioTipoImplemento;
        private readonly RepositorioChecklistImplemento repositorioChecklistImplemento;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarTipoImplemento(RepositorioTipoImplemento repositorioTipoImplemento,
                                              RepositorioChecklistImplemento repositorioChecklistImplemento,
                                              UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTipoImplemento = repositorioTipoImplemento;
            this.repositorioChecklistImplemento = repositorioChecklistImplemento;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }



        public async Task<IEnumerable<EventMessage>> Handle(CadastrarTipoImplemento request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome, request.ChecklistImplemento);

            var erros = await PreValidacao(atributos, cancellationToken).NoSync();

            if (erros != null)
                return erros;

            // A new identity is requested only after validation passes, so rejected commands never
            // call CriarNovaIdentidade.
            var identidade = await repositorioTipoImplemento.CriarNovaIdentidade(cancellationToken).NoSync();

            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarTipoImplementoComIdentidade request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome, request.ChecklistImplemento);

            var erros = await PreValidacao(atributos, cancellationToken).NoSync();

            if (erros != null)
                return erros;

            var identidade = new IdentidadeTipoImplemento(request.Identidade);

            // Validation runs before this lookup, so a command with both a duplicate name and a
            // taken identity reports the name conflict.
            var identidadeEncontrada = await repositorioTipoImplemento.Existe(identidade, cancellationToken).NoSync();

            if (identidadeEncontrada)
                return Resultado.Evento(new IdentidadeTipoImplementoJaExiste(request.Identidade));

            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }

        /// <summary>
        /// Returns null when every check passes, and otherwise a single-event result for the first
        /// failure. The name is checked before the checklist, so a duplicate name is reported even
        /// when the checklist is also missing. Callers test for null, not for an empty list.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            bool nomeFoiEncontrado = await repositorioTipoImplemento.NomeExiste(atributos.Nome, cancellationToken).NoSync();

            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeTipoImplementoJaExiste(atributos.Nome.Valor));

            // The checklist is optional, and a null identity skips the existence query.
            if (atributos.ChecklistImplemento != null)
            {
                bool checklistImplementoFoiEncontrado = await repositorioChecklistImplemento.Existe(atributos.ChecklistImplemento, cancellationToken).NoSync();

                if (!checklistImplementoFoiEncontrado)
                    return Resultado.Evento(new ChecklistImplementoNaoEncontrado(atributos.ChecklistImplemento.Valor));
            }

            return null;
        }

        /// <summary>
        /// Final step shared by both public handlers; it adds the aggregate without rechecking, so
        /// both callers must have finished validation and identity checks first.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeTipoImplemento identidade, Atributos atributos, CancellationToken cancellationToken)
        {
            var tipoImplemento = new TipoImplemento(identidade, atributos.Nome, atributos.ChecklistImplemento);

            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioTipoImplemento.Adicionar(tipoImplemento, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // Event values are read back from the constructed aggregate, and with no checklist the
            // ?. operator yields a null checklist value.
            return Resultado.Evento(new TipoImplementoCadastrado(tipoImplemento.Identidade.Valor,
                                                                 tipoImplemento.Nome.Valor,
                                                                 tipoImplemento.ChecklistImplemento?.Valor));
        }


        /// <summary>
        /// Converts raw request values into domain value types once, so validation and construction
        /// use the same objects. For example, checklistImplemento 7 becomes
        /// IdentidadeChecklistImplemento(7), while null stays a null reference.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;
            public readonly IdentidadeChecklistImplemento ChecklistImplemento;


            public Atributos(string nome, int? checklistImplemento)
            {
                Nome = new NomeEntidade(nome);
                ChecklistImplemento = checklistImplemento.HasValue
                                          ? new IdentidadeChecklistImplemento(checklistImplemento.Value)
                                          : null;

            }
        }
    }
}
