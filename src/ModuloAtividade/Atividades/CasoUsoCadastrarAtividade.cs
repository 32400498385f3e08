/*
 * Registers a new atividade through either of two commands. One command lets the repository
 * generate the identity; the other uses an identity supplied by the caller. Both commands convert
 * their raw fields into the Atributos value objects and run the same PreValidacao. They then share
 * one private Handle that builds the aggregate, adds it inside a unit of work and reports
 * AtividadeCadastrada. Each rejection returns a single event, and nothing is added in that case.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoAplicativo;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoAtividade;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Application;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Atividades
{
    internal sealed class CasoUsoCadastrarAtividade
        : CommandHandler<CadastrarAtividade>
        , CommandHandler<CadastrarAtividadeComIdentidade>
    {
        private readonly RepositorioAplicativo repositorioAplicativo;
        private readonly RepositorioAtividade repositorioAtividade;
        private readonly RepositorioTipoAtividade repositorioTipoAtividade;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarAtividade(RepositorioAplicativo repositorioAplicativo, RepositorioAtividade repositorioAtividade, RepositorioTipoAtividade repositorioTipoAtividade, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioAplicativo = repositorioAplicativo;
            this.repositorioAtividade = repositorioAtividade;
            this.repositorioTipoAtividade = repositorioTipoAtividade;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarAtividade request, CancellationToken cancellationToken)
        {
            // The raw tipo, name and aplicativo values become value objects once here, and both
            // validation and construction use them.
            var atributos = new Atributos(request.IdentidadeTipoAtividade, request.Nome, request.Aplicativo);

            // PreValidacao returns null when every check passes; any other value is the rejection
            // event to return as-is.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null)
                return erros;

            // A new identity is requested only after validation passes, so a rejected request does
            // not consume one.
            var identidade = await repositorioAtividade.CriarNovaIdentidade(cancellationToken).NoSync();
            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarAtividadeComIdentidade request, CancellationToken cancellationToken)
        {
            // This overload runs the same checks, then adds one more check on the supplied
            // identity.
            var atributos = new Atributos(request.IdentidadeTipoAtividade, request.Nome, request.Aplicativo);

            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null)
                return erros;

            // Validation runs before the identity check. A request with a duplicate name and a
            // duplicate identity therefore gets NomeAtividadeJaExiste.
            var identidade = new IdentidadeAtividade(request.Identidade);
            var identidadeEncontrada = await repositorioAtividade.Existe(identidade, cancellationToken).NoSync();
            if (identidadeEncontrada)
                return Resultado.Evento(
                    new IdentidadeAtividadeJaExiste(request.IdentidadeTipoAtividade, request.Identidade));

            // The request is passed as a CadastrarAtividade, which compiles only because
            // CadastrarAtividadeComIdentidade converts to that type.
            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        /// <summary>
        /// Groups the validated inputs so both public handlers can pass them as one value. As a
        /// readonly struct it is passed by value and cannot be changed after construction.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly IdentidadeTipoAtividade TipoAtividade;
            public readonly NomeEntidade Nome;
            public readonly IdentidadeAplicativo Aplicativo;

            public Atributos(int tipoAtividade, string nome, int aplicativo)
            {
                TipoAtividade = new IdentidadeTipoAtividade(tipoAtividade);
                Nome = new NomeEntidade(nome);
                Aplicativo = new IdentidadeAplicativo(aplicativo);
            }
        }

        /// <summary>
        /// Checks run in a fixed order: name uniqueness, then tipo atividade existence, then
        /// aplicativo existence. The first failure returns its event and skips the rest. For
        /// example, a taken name with an unknown tipo reports only NomeAtividadeJaExiste.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado = await repositorioAtividade.NomeExiste(atributos.Nome, cancellationToken).NoSync();
            if (nomeFoiEncontrado)
                return Resultado.Evento(
                    new NomeAtividadeJaExiste(atributos.Nome.Valor));

            var tipoAtividadeFoiEncontrada = await repositorioTipoAtividade.Existe(atributos.TipoAtividade, cancellationToken).NoSync();
            if (!tipoAtividadeFoiEncontrada)
                return Resultado.Evento(
                    new TipoAtividadeNaoEncontrada(atributos.TipoAtividade.Valor));

            var aplicativoFoiEncontrado = await repositorioAplicativo.Existe(atributos.Aplicativo, cancellationToken).NoSync();
            if (!aplicativoFoiEncontrado)
                return Resultado.Evento(
                    new AplicativoNaoEncontrado(atributos.Aplicativo.Valor));

            // Null is the pass signal that the callers test with erros != null.
            return null;
        }

        /// <summary>
        /// Creates the aggregate from the identity and attributes, then adds it through Adicionar
        /// inside a unit of work. Commit is reached only after Adicionar completes.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeAtividade identidade, Atributos atributos, CadastrarAtividade request, CancellationToken cancellationToken)
        {
            var atividade
                = new Atividade(identidade, atributos.TipoAtividade, atributos.Nome, atributos.Aplicativo);

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioAtividade.Adicionar(atividade, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event reads its values back from the constructed aggregate rather than from the
            // request fields.
            return Resultado.Evento(
                new AtividadeCadastrada(
                    atividade.Identidade.Valor,
                    atividade.TipoAtividade.Valor,
                    atividade.Nome.Valor,
                    atividade.Aplicativo.Valor));
        }
    }
}
