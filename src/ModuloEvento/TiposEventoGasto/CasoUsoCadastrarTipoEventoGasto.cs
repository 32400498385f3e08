/*
 * Registers a new expense event type, using either an identity generated by the repository or one
 * supplied by the caller. Both command handlers first run the shared name-uniqueness check and
 * then settle the identity. They then hand off to one private method that builds the aggregate,
 * adds it inside a unit of work and returns the registration event. Conflicts come back as event
 * messages and stop the flow before anything is written.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoGasto;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoGasto.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoGasto;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPessoa.AgregadoPessoa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoGasto
{
    internal sealed class CasoUsoCadastrarTipoEventoGasto : CommandHandler<CadastrarTipoEventoGasto>,
        CommandHandler<CadastrarTipoEventoGastoComIdentidade>
    {
        private readonly RepositorioTipoEventoGasto repositorioTipoEventoGasto;
        private readonly RepositorioPessoa repositorioPessoa;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarTipoEventoGasto(RepositorioTipoEventoGasto repositorioTipoEventoGasto,
            RepositorioPessoa repositorioPessoa, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTipoEventoGasto = repositorioTipoEventoGasto;
            this.repositorioPessoa = repositorioPessoa;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarTipoEventoGasto request,
            CancellationToken cancellationToken)
        {
            // The name is wrapped once so that the uniqueness check and the new aggregate use the
            // same value object.
            var atributos = new Atributos(request.Nome);

            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null)
                return erros;

            // The name check runs before this call, so no identity is requested from the
            // repository for a name that is already taken.
            var identidade = await repositorioTipoEventoGasto.CriarNovaIdentidade(cancellationToken).NoSync();

            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarTipoEventoGastoComIdentidade request,
            CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome);

            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null)
                return erros;

            var identidade = new IdentidadeTipoEventoGasto(request.Identidade);

            // This check follows the name check, so a request whose name and identity both clash
            // gets only the name-exists event.
            var identidadeEncontrado = await repositorioTipoEventoGasto.Existe(identidade, cancellationToken).NoSync();

            if (identidadeEncontrado)
                return Resultado.Evento(new IdentidadeTipoEventoGastoJaExiste(request.Identidade));

            // Passing this request where the shared method expects a CadastrarTipoEventoGasto
            // compiles only because this command type converts to that one.
            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        /// <summary>
        /// Returns null when the name is free and a single name-exists event otherwise; callers
        /// treat any non-null result as the final answer.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos,
            CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado = await repositorioTipoEventoGasto.NomeExiste(atributos.Nome, cancellationToken)
                .NoSync();

            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeTipoEventoGastoJaExiste(atributos.Nome.Valor));

            return null;
        }

        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeTipoEventoGasto identidade,
            Atributos atributos, CadastrarTipoEventoGasto request, CancellationToken cancellationToken)
        {
            var tipoEvento = new Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoGasto.TipoEventoGasto(
                identidade, atributos.Nome);

            // If Adicionar throws, Commit is skipped and the exception leaves the method before
            // any event is built.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioTipoEventoGasto.Adicionar(tipoEvento, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event reads identity and name back from the aggregate rather than from the
            // request, so a generated identity is reported to the caller.
            return Resultado.Evento(
                new TipoEventoGastoCadastrado(tipoEvento.Identidade.Valor, tipoEvento.Nome.Valor));
        }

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
