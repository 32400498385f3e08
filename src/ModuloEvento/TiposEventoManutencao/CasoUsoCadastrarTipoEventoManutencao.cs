/*
 * Registers a new maintenance event type, using either a repository-generated identity or one
 * given in the command. Each public handler checks that the name is unused, then obtains or
 * verifies the identity. It then delegates to a private method that creates the aggregate, adds it
 * within a unit of work and reports the registration. A taken name or identity is answered with a
 * single event, and nothing is written.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoManutencao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoManutencao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoManutencao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPessoa.AgregadoPessoa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoManutencao
{
    internal sealed class CasoUsoCadastrarTipoEventoManutencao : CommandHandler<CadastrarTipoEventoManutencao>,
        CommandHandler<CadastrarTipoEventoManutencaoComIdentidade>
    {
        private readonly RepositorioTipoEventoManutencao repositorioTipoEventoManutencao;
        private readonly RepositorioPessoa repositorioPessoa;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarTipoEventoManutencao(RepositorioTipoEventoManutencao repositorioTipoEventoManutencao,
            RepositorioPessoa repositorioPessoa, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTipoEventoManutencao = repositorioTipoEventoManutencao;
            this.repositorioPessoa = repositorioPessoa;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarTipoEventoManutencao request,
            CancellationToken cancellationToken)
        {
            // Building the name value object once lets the pre-validation and the aggregate
            // constructor share it.
            var atributos = new Atributos(request.Nome);

            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null)
                return erros;

            // Because pre-validation has already passed, a fresh identity is created only for a
            // name that is not yet in use.
            var identidade = await repositorioTipoEventoManutencao.CriarNovaIdentidade(cancellationToken).NoSync();

            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarTipoEventoManutencaoComIdentidade request,
            CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome);

            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null)
                return erros;

            var identidade = new IdentidadeTipoEventoManutencao(request.Identidade);

            // Checked after the name, so when both the name and the identity are already used the
            // caller sees only the name conflict.
            var identidadeEncontrado =
                await repositorioTipoEventoManutencao.Existe(identidade, cancellationToken).NoSync();

            if (identidadeEncontrado)
                return Resultado.Evento(new IdentidadeTipoEventoManutencaoJaExiste(request.Identidade));

            // This call binds to the private overload, which requires this command to convert to
            // CadastrarTipoEventoManutencao.
            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        /// <summary>
        /// Yields null when no type has this name, or one name-exists event when one does; both
        /// handlers return a non-null result unchanged.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos,
            CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado = await repositorioTipoEventoManutencao.NomeExiste(atributos.Nome, cancellationToken)
                .NoSync();

            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeTipoEventoManutencaoJaExiste(atributos.Nome.Valor));

            return null;
        }

        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeTipoEventoManutencao identidade,
            Atributos atributos, CadastrarTipoEventoManutencao request, CancellationToken cancellationToken)
        {
            var tipoEvento = new Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoManutencao.
                TipoEventoManutencao(identidade, atributos.Nome);

            // Adding and committing share this unit of work; Commit is reached only after
            // Adicionar completes, and the block disposes the unit of work on every exit.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioTipoEventoManutencao.Adicionar(tipoEvento, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // Identity and name for the event come from the new aggregate, so a generated identity
            // is reported back to the caller.
            return Resultado.Evento(
                new TipoEventoManutencaoCadastrado(tipoEvento.Identidade.Valor, tipoEvento.Nome.Valor));
        }

        /// <summary>
        /// Holds the values taken from either command, so both handlers pass one argument to the
        /// checks and to the aggregate constructor.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;

            public Atributos(string nome)
            {
                Nome = new NomeEntidade(nome);
            }
        }
    }
}
